using System;
using System.Runtime.InteropServices;

namespace HCM6thAWSCNodeEdit
{
    /// <summary>
    /// Same fields in the same order as HCM2010_MovementInformation and HCM7thMovementInformation.
    /// These are still separate types with no conversion between them.
    /// </summary>
    [Serializable()]
    public struct HCM6thMovementInformation
    {
        /// <summary>
        /// Exactly 5 bytes are copied inline, so the array must be allocated with at least 5
        /// entries before marshalling.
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
    /// Approach record with fixed-size tables. Every array must be allocated to at least its
    /// SizeConst before marshalling. Copying the struct shares the arrays rather than duplicating
    /// them.
    /// </summary>
    [Serializable()]
    public struct HCM6thApproachInformation
    {
        public int numberOfLanes;                                           // THe below two fields are used for the TWSC intersection, the below comments explain the TWSC case
        public int numberOfMovements;
        //TWSC Commenting
        //DESC: A string array of approach record names which have a turning movement commin from them into the current approach instance
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        /// <summary>
        /// Here 0 to 3 mean uncontrolled, 2-way, 4-way and yield. HCM6thApproachInformationT uses 3
        /// and 4 for TWSC cases, so the same number means different things in the two structs.
        /// </summary>
        public int signControl;                                            // Possible values for this: 0 - uncontrolled, 1 - 2way stop, 2 - 4way stop, 3 - yield
        /// <summary>
        /// Integer form of HCM6thGeometryGroupCode. The listed numbers match that enum, so a direct
        /// cast converts between them.
        /// </summary>
        public int GeometryGroupCode;                                       // Geometry Group Code. Possible values for this are: 0 - GeometryGroup1, 1 - GeometryGroup2, 2 - GeometryGroup3a, 3 - GeometryGroup3b, 4 - GeometryGroup4a, 5 - GeometryGroup4b, 6 - GeometryGroup5, 7 - GeometryGroup6
        public double controlDelay_approach;                                // The average control delay, measured in seconds per vehicle
        /// <summary>
        /// One ANSI byte for the letter.
        /// </summary>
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
        /// I1 makes each flag one byte, 8 bytes in all, instead of 4 bytes per flag under default
        /// bool marshalling. Sized 8 like movementsAtIntersection.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_DoMovementsExistAtApproach;                     // something in the @currentApproach at want_Lookup_Movement_Number has one
        /// <summary>
        /// This and the next four tables hold 8 entries each, the same count as
        /// movementsAtIntersection.
        /// </summary>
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
        /// 10 * 8 = 80 one-byte flags, one per pairing of the 10 lanes in lanesAtIntersection with
        /// the 8 movement slots. The flattening order must match on both sides.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_Relationship_Movement_Lane;                     // indicates if movement exists in a specific lane
        /// <summary>
        /// 80 doubles in the same 10-by-8 shape as the flags above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8)]
        public double[] table_Volumes_Movement_Lane;                        // indicates if movement exists in a specific lane
        /// <summary>
        /// Same 80-entry, one-byte-per-flag shape as table_Relationship_Movement_Lane.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 8, ArraySubType = UnmanagedType.I1)]
        public bool[] table_PrimaryMovement_Lane;                           // indicates whether this is a primary movement in a lane


        /// <summary>
        /// 40 bytes = 8 names × 5 bytes, the same 5-byte width as recordName.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public sbyte[] sortedApproachesRecordNames;         // This is the sorted array of movement record Names

        /// <summary>
        /// Eight movement structs are stored inline. Each element's own 5-byte arrays must also be
        /// allocated before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM6thMovementInformation[] movementsAtIntersection;             // Stores the information related to the movements atIntersection; first this array holds information as stored in the Synchro file; later in __allInputsInitializationChecker( the _Flowrate, _hasperceivedDelayBeenBypassed... variables are determined for each movement belonging to the ith approach - sbyte(dot)dll 

        /// <summary>
        /// Ten lane structs inline, matching the lane dimension of the 10 * 8 tables.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM6thLaneInformation[] lanesAtIntersection;        // this holds the information of the lane
    }

    /// <summary>
    /// Numbering 0 to 7 must stay in step with the values documented on GeometryGroupCode.
    /// </summary>
    public enum HCM6thGeometryGroupCode
    {
        GeometryGroup1 = 0,
        GeometryGroup2 = 1,
        GeometryGroup3a = 2,
        GeometryGroup3b = 3,
        GeometryGroup4a = 4,
        GeometryGroup4b = 5,
        GeometryGroup5 = 6,
        GeometryGroup6 = 7
    };

    /// <summary>
    /// Top-level input for one intersection. approachesAtIntersection embeds 10 approaches, each
    /// carrying 8 movements and 10 lanes, so the marshalled block grows with every nested array.
    /// </summary>
    [Serializable()]
    public struct HCM6thIntersectionInformation
    {
        public double threshold;                                            // Threshold longest cycle orcycle matches - default value from the sbyte(dot)cpp is 131666.67 - Received from SynchroDlg(:scs)
        public double alpha;                                                // Its a lambda, personal weight factor on delay compared to qLength - default value from the sbyte(dot)cpp is 0, - Received from SynchroDlg(:scs)   
        public double lenghtOfAnalysisPeriod;                                   // period for which we will reckon the results, - default value from the sbyte(dot)cpp is 1 - Received from @SynchroDlg(:scs) 
        /// <summary>
        /// At most 10 approaches fit, because approachesAtIntersection is fixed at 10.
        /// </summary>
        public int numberOfApproaches;                                   // The number of approaches at this intersection - user sets this value
        public int nodeType;                                              // This is the type of node at the intersection - user sets this: e.g. AWSC
        public int numberOfItererationsForConvergence;                    // number of iterations used for convergence

        public int capacity;                                               // adaption do not know the use to which value is set as zero
        public double controlDelay_intersection;                                // The average control delay per intersection
        public char levelOfService_intersection;                                // Level of Service at the itersection 
        /// <summary>
        /// Always 10 approach structs when marshalled, whatever numberOfApproaches says. Unused
        /// slots still need their arrays allocated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM6thApproachInformation[] approachesAtIntersection;       // Stores the data received from the sbyte(dot)cpp; the index in each approach will be changed in _processAndSortIntegrationInfo for each approach - sbyte(dot)dll
    }
    /// <summary>
    /// Same shape as HCM2010_TWSC_IN, but with no Pack set, so default packing applies here instead
    /// of Pack = 4. The error buffer is again fixed at 100 bytes.
    /// </summary>
    [Serializable()]
    public struct HCM6th_AWSC_IN
    {
        public int concernedIntersectionID;
        public int isIntersectionCompliant;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;
        public HCM6thIntersectionInformation IntersectionInformation;

    }

    /// <summary>
    /// Values 0 to 2 with no gaps. A default field of this type reads as AWSC.
    /// </summary>
    public enum FormType
    {
        AWSC = 0,
        TWSC = 1,
        TWSCPed = 2
    };

    /// <summary>
    /// Per-lane inputs and results. Both name arrays are fixed at 5 bytes inline.
    /// </summary>
    [Serializable()]
    public struct HCM6thLaneInformation
    {
        /// <summary>
        /// Must be allocated with at least 5 entries before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;                            // MACRO-DEFINED 5: added here for easiness of returning values to the .cpp instead of having multiple types used, the record name of the lane
        public int destinationNodeID;                                       // node integer id of the node this lane connects to
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationNodeApproachName;             // approach name (parent approach record name for this movement) - used to identify which destination approach this lane leads to

        public double laneFlowRate;                     // Flow rate of the lane
        public int volume;                      // volume of vehicles in the lane
        public double proportionOfLeftTurningVehicles;  // proportion of the total volume of vehicles which belongs to a left-turning movement
        public double proportionOfRightTurningVehicles; // proportion of the total volume of vehicles which belongs to a right-turning movement
        public double proportionOfThruVehicles; // proportion of the total volume of vehicles which belongs a thru movement
        public double proportionOfHeavyVehicles; // proportion of the total volume of vehicles which are heavy vehicles (class 4-13)..
        public double initialDepartureHeadway; // the headway before the saturation headway adjustment factor has been applied
        /// <summary>
        /// One byte under I1. Without it the flag would take 4 bytes and shift the doubles after
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool flagForConvergence;
        public double saturationHeadwayAdjustment;      // a factor of user interest, the saturation headway in the lane is to be multiplied or divided by this factor - there is a long list of heuristics the user should be aware of for accurately setting this value
        public double computedDepartureHeadway;         // the time between sequential arrivals by vehicles at the of a queue on the stopbar
        /// <summary>
        /// For example, laneFlowRate 450 and capacity 600 give 450 / 600 = 0.75. Above 1 the flow
        /// exceeds capacity.
        /// </summary>
        public double degreeOfUtilization;              // lane flow / capacity
        public double capacity;                 // how many vehicles per hour can pass through the measure lane in one hour
        public double serviceTime;                      // The seamingly same as computedDepartureHeadway:: effective time after taking a TimeWastedOn ArrivingAtStopline into account
        public double controlDelay;                     // the delay experience by the first vehicle in the lane (either due to a signal or 2 or 4 way stop)
        /// <summary>
        /// One ANSI byte for the letter.
        /// </summary>
        public char levelOfService_lane;                // A-F level of service as determined by the control delay in the lane
        public double queueLength;
    }
    // What is a Lane Group? A lane group is collection of lanes where vehicles will arrive at the same aggregate rate, experience the same stopped delay, and receive the same degree of service.  Each lane group is represented by a 10digit index number which holds data collectively for collection of lanes (6)

    [Serializable()]
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM6thApproachInformationT
    {

        /// <summary>
        /// This type sets Sequential with no Pack, so doubles align to 8 bytes rather than 4. Field
        /// order and padding must match the unmanaged definition.
        /// </summary>
        public int numberOfLanes;                                           // THe below two fields are used for the TWSC intersection, the below comments explain the TWSC case
        public int numberOfMovements;
        //TWSC Commenting
        //DESC: A string array of approach record names which have a turning movement commin from them into the current approach instance
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;
        /// <summary>
        /// Here only 3 and 4 appear, meaning something different from signControl in
        /// HCM6thApproachInformation.
        /// </summary>
        public int signControl;                                             // Possible values for this:3 - TWSC, 4 - TWSC with pedestrian calculation
        public int median;                                                  // Possible values for this: 1 - isNone, 2 - hasSmallMedian, 3 - isRaisedOrMedianStorage, in the alpha version - this is being interpreted as the thickness of the median in feet, as opposed to the type of medium    
        public int pedVolume;                                               // Pedestrian volume - eh/hour - ignored for 2010 and 2016
        /// <summary>
        /// Uses 1 and 2, not 0 and 1, so a default instance with 0 holds neither answer.
        /// </summary>
        public int twoWayLeftTurnLane;                                      // 1- No , 2- Yes , its essentially, a bool [Pg 134]Chpt 19
        public int numberOfVehiclesInMedianStorage;                         // Number of vehicles already occupying the median listed in 19-7
        /// <summary>
        /// I1 keeps this and the following flags at one byte each.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool flagDidUserOverrideNumberOfVehiclesInMedianStorage;     // userDidOverride==true && vehicleHasOccupiedTheStorageLine==true =>  use the medianStoage Variable exactly as user sets it
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalPresent;                                // Does an upstream signal exist (right now used for the 2016 HCM)
        [MarshalAs(UnmanagedType.I1)]
        public bool isDownstreamSignalPresent;                              // Does a downstream signal also exist (right now used for the 2016 HCM)
        public double lengthOfUpstreamSignalSegment;                        // Distance in miles between the upstream signal and major street TWSC intersection? (right now used for the 2016 HCM)
        public double speedOfUpstreamSignalSegment;                         // How fast are the vehicles traveling between the intersection and the upstream segment (right now used for the 2016 HCM)
        public double cycleLengthOfUpstreamSignal;                          // How long is the cycle length of the upstream signal (right now used for the 2016 HCM)
        public int numberOfVehiclesInPlatoon;                               //number of vehicles in Platoon either directly from the glance file  or from the arrival type [see Tbl 19-12]
        [MarshalAs(UnmanagedType.I1)]
        public bool doesUpstreamRefPhasePointToNode;                  // its value depends on whether the upstream TL reference phase code direction that points towards the node 
        /// <summary>
        /// In milliseconds, not seconds.
        /// </summary>
        public double offsetCoordinatedUpstreamPhase;                       // the offest of the TL reference phase in milliseconds
        /// <summary>
        /// 30 one-byte flags = 3 movements × 10 lanes. With I1 this is 30 bytes instead of 120.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I1)]
        public bool[] table_MovementsPresentInLane;                            // this is the 3x10 arrray which stores the binray information pattern table 17-4 which determines if each of the three possible movements actually can be observed in each lane group number
        /// <summary>
        /// Same 3-by-10, one-byte-per-flag shape as table_MovementsPresentInLane.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I1)]
        public bool[] table_PrimaryMovementInLane;                             // this is the 3x10 array which stores the table AnalysisTable--StudentEd-HCM2010-P19-Instructions:text[68:12:19:write]--HCM2010_Pg784_Table18-5-2.jpg
        /// <summary>
        /// 30 doubles in the same 3-by-10 shape as the two flag tables above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public double[] table_ProportionMovementInLane;                             // this is the 3x10 array which stores the table AnalysisTable--StudentEd-HCM2010-P19-Instructions:text[68:12:19:write]--HCM2010_Pg890_Table19-9.jpg

        public double controlDelay_approach;                            // The average control delay, measured in seconds per vehicle
        public char levelOfService_approach;                            // The level of service on the approach, a value from A to F
        /// <summary>
        /// Eight movement structs inline, each with its own 5-byte arrays to allocate.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public HCM6thMovementInformationT[] movementsAtIntersection;             // The double array holding the important 8  variables of each movement

        /// <summary>
        /// Each of these four is a full HCM6thMovementInformationT stored inline after the array,
        /// adding its whole size and needing its own arrays allocated.
        /// </summary>
        public HCM6thMovementInformationT movementU;                            // U turning movement
        public HCM6thMovementInformationT movementLeft;                         // Left turning movement of any of the 4 possible approaches
        public HCM6thMovementInformationT movementThru;                         // Thru turning movement of any of the 4 possible approaches
        public HCM6thMovementInformationT movementRight;                        // Right turning movement of any of the 4 possible approaches

        /// <summary>
        /// This attribute still binds to actualCapacity_Lane; the comment line between them doesn't
        /// detach it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        // CALCULATED FIELDS FOR LANE #
        public double[] actualCapacity_Lane;                            // actual capacity of lane
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] delayMinorApproach_Lane;                        // delay for thru-traffic in minor approaches
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] queueLength_Lane;                               // queue length from stop line getting total delay by multiplyiing by #vehicles in this lanegroup with the margin of 5%
        /// <summary>
        /// One byte per lane letter, 10 lanes like the other per-lane arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public sbyte[] levelOfService_lane;                             // LOS from stop sign or from multiway stop - level of service------see-also HCM2010_Pg911_CordingCode2.JPG
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public double[] volumeToCapacityRatio;                          // V/c ratio of
    }

    /// <summary>
    /// Same field list as HCM2010_MovementInformationT, but with no Pack. peakHourFactor lands at
    /// offset 24 here versus 20 there, so the two layouts are not interchangeable.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential)]
    public struct HCM6thMovementInformationT
    {
        /// <summary>
        /// Exactly 5 bytes inline, so the array needs at least 5 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] recordName;           // this is the recordName of the movement, e.g. E3L0
        public int numberOfLanes;                                                   // this indicates the number of lanes in the movement
        public int volume;                                                          // volume of vehicles approaching the intersection - veh/hour
        public int peds;                                                            // The volume of pedestrians crossing the approach in a given hour
        public double peakHourFactor;                                               // user given value - what percent of the hour do the vehicles arrive?
        public double growthFactor;                                                 // The percentage per year at which volumes are increasing. e.g. 5 will increase volumes 5% per year
        public double proportionOfHeavyVehicles;                                    // Percentage of heavy vehicles that belong to a movement
        public int sharedCode;                                                      // this is always 1, not used in SIDRA
        public int width;                                                           // measured in feet, available lateral storage space that vehicles have to maneuver when encroaching the path of crossing vehicles
        public double storage;                                                      //length of a movement in feet
        public int grade;                                                           //measured in percentage, = rise/run * 100
        public int rightChannelized;                                                // Possible values for this are: 1 - none, 2 - channelized, 3 - OverLap
        public int rightRadius;                                                     // The radius of a right turn channel, measured in feet
        public double trafficInSharedLane;                                          // Proportion of volume. Measures how the traffic proportion breaks down in a shared lane
        public int destinationNode;                                                 // node ID of the destination connection
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public sbyte[] destinationApproachRecordName;          // This record name tells us which approach does this movemnt point to

        public double _flowRate; // computed field. This exists so that Synchro can make updates. -> The rate at which vehicles arrive at a stop bar, measured in vehicles per hour
        public double _conflictingFlowRate;// computed field The rate at which conflicting flow enters the potential conflict space
        public double _conflictingFlowRate_stage1;// computed field
        public double _conflictingFlowRate_stage2;// computed field
        public double _criticalHeadway;// computed field - Smallest gap at which drivers are willing to enter the potential conflict space
        /// <summary>
        /// One byte under I1. The same holds for each didUserChange flag below.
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
        public double _potentialCapacity;// computed field - the opportunity for a minor movement to cross or merge with conflicting vehicles
        public double _potentialCapacity_stage1;// computed field
        public double _potentialCapacity_stage2;//computed field
        public double proportionTimeBlockedByPlatoon;//computed field - calculates time for minor movements to completely clear a conflict - after 2 ranch the platoon is said to start clearing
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
        /// One byte, since the default CharSet for struct layout is Ansi.
        /// </summary>
        public char LOS_Movement;//myOutput_Movement.LOS
        public double QueueLength_Movement;//myOutput_Movement.queueLength
        public double volumeToCapacityRatio; //myOutput_Movement.vcRatio
    }
    /// <summary>
    /// Holds 10 approaches in the array plus four more approach structs inline, each carrying its
    /// own fixed tables.
    /// </summary>
    [Serializable()]
    public struct HCM6thIntersectionInformationT
    {

        public double lenghtOfAnalysisPeriod;                                   // period for which we will reckon the results, - default value from the sbyte(dot)cpp is 1 - Received from @SynchroDlg(:scs) 
        public int numberOfApproaches;                                   // The number of approaches at this intersection - user sets this value
        public int nodeType;                                              // This is the type of node at the intersection - user sets this: e.g. AWSC - TWSC,
        public double vehicleLength;                                // adjust for the background adjustment factors
        public double pedSpeed;                                     // adjust for the pedestrian calculations

        /// <summary>
        /// 18 one-byte flags. The array needs at least 18 entries before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18, ArraySubType = UnmanagedType.I1)]
        public bool[] doesMovementExist;

        /// <summary>
        /// One byte under I1.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool isUpstreamSignalIncludedInAnalysis;

        public double controlDelay_intersection;                                // The average control delay per intersection

        /// <summary>
        /// Always 10 approach structs when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public HCM6thApproachInformationT[] approachesAtIntersection;       // Stores the data received from the sbyte(dot)cpp; the index in each approach will be changed in _processAndSortIntegrationInfo for each approach - sbyte(dot)dll

        // will already contain NE every time code arrives here so NE has actual values upon entering the .dll AND the approaches will be sorted
        public HCM6thApproachInformationT majorApproach1;
        /// <summary>
        /// Assigning an approach here copies its value fields, but its array fields still point at
        /// the same arrays as the source.
        /// </summary>
        public HCM6thApproachInformationT majorApproach2;
        public HCM6thApproachInformationT minorApproach1;
        public HCM6thApproachInformationT minorApproach2;
    }
    /// <summary>
    /// Pack = 4 with Ansi chars. The error text is fixed at 100 bytes.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Ansi)]
    public struct HCM6th_TWSC_IN
    {
        public int concernedIntersectionID;

        public int isIntersectionCompliant;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;

        public HCM6thIntersectionInformationT IntersectionInformation;
    }
}
