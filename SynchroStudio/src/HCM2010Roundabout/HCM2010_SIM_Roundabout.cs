using GrapHelpUnit;

namespace HCM2010Roundabout
{
    /// <summary>
    /// RB_NONE_CASE is 0, the default for any enum field, so a newly created leg reads as the none
    /// case until it is assigned.
    /// </summary>
    public enum HCM2010_SIM_RoundaboutApproachCase
    {
        RB_NONE_CASE = 0,   // No applicable case... we should NEVER have this value...
        RB_L_TR_CASE = 1,   // "L-TR" type: One lane left turn and one o more lanes for thru-right turn
        RB_LT_TR_CASE = 2,  // "LT-TR" type: One or more lanes with left-through turn and one or more lanes for thru-right turn
        RB_L_LTR_CASE = 3,  // "L-LTR" type: One lane left turn and one or more lanes for left-thru-right sharing
        RB_LTR_R_CASE = 4   // "LTR-R" type: One or more lanes for left-thru-right sharing, plus one lane for a right turn
    }

    public struct HCM2010_SIM_RoundaboutLane
    {
        /// <summary>
        /// Both move bytes hold flags combined with bitwise OR. Test a single move with AND, not
        /// equality, since a shared lane sets several bits.
        /// </summary>
        public byte mDesignatedMoves;       // RB_LEFT_TURN | RB_THROUGH | RB_RIGHT_TURN
        public byte mAssumedMoves;          // RB_LEFT_TURN | RB_THROUGH | RB_RIGHT_TURN
        public float mLaneUtilization;      // Lane trafic
        public float mLaneFlowRate;         // Lane flow rate
        public int mPasCarFlowRate;         // Passenger car flow rate
        public float mVehFlowRate;          // Adjusted lane flow rate (passenger car plus large vehicles)
        public float mPasCarCapacity;       // Passenger car capacity
        public float mVehCapacity;          // Passenger adjusted capacity
        public float mVolumeToCapacity;     // VoC
        public float mControlDelay;         // Control delay
        public string mLegLaneLOS;
        public float mLane95PercentileQueue;        // 95% queue
        public float mLaneHeavyVehAdjustFactor;
    }

    /// <summary>
    /// Values run 0 to 2 with no gaps.
    /// </summary>
    public enum HCM2010_SIM_RoundaboutLaneType
    {
        RB_LEFT_LANE = 0,
        RB_RIGHT_LANE = 1,
        RB_BYPASS_LANE = 2
    };

    /// <summary>
    /// mRoundaboutLanes is an array reference. A default leg has it null, and copies of a leg share
    /// the same lane array.
    /// </summary>
    public struct HCM2010_SIM_RoundaboutLeg
    {
        public HCM2010_SIM_RoundaboutLane[] mRoundaboutLanes;
        public int mRoundaboutEntryLanes;
        /// <summary>
        /// Defaults to RB_NONE_CASE until a case is assigned.
        /// </summary>
        public HCM2010_SIM_RoundaboutApproachCase mRoundaboutApproachCase;
        public int mLegAdjVehFlowRate;
        public int mLegPassCarFlowRate;
        public float mApproachVehFlowRate;
        public int mCirculatingFlowRate;
        public int mExitingFlowRate;
        public int mPedFlowRate;
        public float mPedCapacityAdjustment;
        public float mApproachDelay;
        public string mApproachLOS;
        public float mLegHeavyVehAdjustFactor;
        public float mMaxVolumeToCapacity;
    }
}
